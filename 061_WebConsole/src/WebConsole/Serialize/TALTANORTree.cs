/*
 * Serializable tree that holds a root node and a selected value. It provides a depth-first lookup
 * by id and a static entry point that diffs two trees through
 * TALTANORTreeNode.GetTreeNodeDiffInfo. The privilege subclass keeps a typed root and mirrors it
 * into the base root.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace WebConsole.Serialize
{
    /// <summary>
    /// generate tree
    /// </summary>
    public class TALTANORTree : TALTANORDataType
    {
        private TALTANORTreeNode rootnodeField;
        [SerializeAttribute(true)]
        public TALTANORTreeNode rootnode
        {
            get { return this.rootnodeField; }
            set { this.rootnodeField = value; }
        }
        public TALTANORTreeNode GetTreeNodeById(string id)
        {
           // The id is checked before the root, so a null id throws even when the tree is empty.
           return GetTreeNodeById(id, this.rootnodeField);
        }

        private TALTANORTreeNode GetTreeNodeById(string id, TALTANORTreeNode root)
        {
            if (id == null)
            {
                throw new ArgumentNullException("id");
            }

            if (root == null)
            {
                return null;
            }

            if (id.Equals(root.id))
            {
                return root;
            }

            // Preorder, depth-first: a node is tested before its children, and when ids repeat the
            // first match in child order wins.
            if (root.children != null && root.children.Count > 0)
            {
                // The foreach casts each item, so a child that is not a TALTANORTreeNode throws
                // InvalidCastException.
                foreach (TALTANORTreeNode childNodeTmp in root.children)
                {
                    TALTANORTreeNode nodeTemp = GetTreeNodeById(id, childNodeTmp);
                    if (nodeTemp != null)
                    {
                        return nodeTemp;
                    }
                }
                return null;
            }
            return null;
        }

        private string selectedField;
        [SerializeAttribute(true)]
        public string selected
        {
            get { return selectedField; }
            set { selectedField = value; }
        }

        public static  List<TALTANORTreeUpdateNode> GetTreeDiffInfo(TALTANORTree oldTree, TALTANORTree newTree)
        {
           
            List<TALTANORTreeUpdateNode> nodeDiffList = new List<TALTANORTreeUpdateNode>();

            // If either tree is null the result is empty, so a tree compared against a null old
            // tree reports no additions.
            if ((oldTree != null) && (newTree != null))
            {
                // The root gets index 0, which is kept only if the root itself comes back as
                // Added.
                TALTANORTreeNode.GetTreeNodeDiffInfo(oldTree.rootnode, newTree.rootnode, nodeDiffList, 0);
            }

            return nodeDiffList;
        }
    }

    /// <summary>
    /// privilege tree for management
    /// </summary>
    public class TALTANORPrivilegeTree : TALTANORTree
    {
        /// <summary>
        /// root node
        /// </summary>
        private TALTANORPrivilegeTreeNode rootnodeField;
        /// <summary>
        /// Hides the base rootnode with its own typed field; the value is also kept in the base
        /// rootnode, so code that holds the tree as an TALTANORTree sees the same root.
        /// </summary>
        [SerializeAttribute(true)]
        public new TALTANORPrivilegeTreeNode rootnode
        {
            get { return this.rootnodeField; }
            set { this.rootnodeField = value; base.rootnode = value; }
        }
    }

}
