/*
 * Serializable tree node used to render trees and to compute incremental updates between two
 * versions of a tree. Nodes link downward through children and upward through a Parent that only
 * Add sets. GetTreeNodeDiffInfo walks an old and a new tree in step, matches children by id, and
 * appends TALTANORTreeUpdateNode copies marked Added, Deleted or Updated to a shared list. The
 * privilege node adds a selected flag built from a privilege, and the update node snapshots a node
 * together with its change type, parent id and insert position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Web.UI;
using ZenvoNor.Model;
using WebConsole.Web.Util;
using ZenvoNor;

namespace WebConsole.Serialize
{
    public class TALTANORTreeNode : TALTANORDataType
    {
        private string idField;
        [SerializeAttribute(true)]
        public string id
        {
            get
            {
                return idField;
            }
            set
            {
                idField = value;
            }
        }
        /// <summary>
        /// Only id, icon, text, title and hasStatusChange take part, so changes to action, target,
        /// enable, status or children leave two nodes equal; the exact runtime type must also
        /// match, so an update node never equals the node it copies.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            TALTANORTreeNode node = obj as TALTANORTreeNode;

            return object.Equals(id, node.id) && object.Equals(icon, node.icon) 
                && object.Equals(text, node.text) && object.Equals(title, node.title) &&object.Equals(hasStatusChange, node.hasStatusChange);
        }

        public override int GetHashCode()
        {
            // Hashes the same fields as Equals; id must not be null here, while a null icon, text
            // or title hashes as the empty string.
            return id.GetHashCode() ^ (icon == null ? string.Empty.GetHashCode() : icon.GetHashCode())
                ^ (text == null ? string.Empty.GetHashCode() : text.GetHashCode()) ^
               (title == null ? string.Empty.GetHashCode() : title.GetHashCode()) ^ hasStatusChange.GetHashCode();
        }
        private string nameField;
        [SerializeAttribute(true)]
        public string text
        {
            get
            {
                return nameField;
            }
            set
            {
                nameField = value;
            }
        }
        private string actionField;
        [SerializeAttribute(true)]
        public string action
        {
            get
            {
                return actionField;
            }
            set
            {
                actionField = value;
            }
        }
        private string titleField;
        [SerializeAttribute(true)]
        public string title
        {
            get
            {
                return titleField;
            }
            set
            {
                titleField = value;
            }
        }
        private string targetField;
        [SerializeAttribute(true)]
        public string target
        {
            get
            {
                return targetField;
            }
            set
            {
                targetField = value;
            }
        }
        private string openIconField;
        [SerializeAttribute(true)]
        public string openicon
        {
            get
            {
                return openIconField;
            }
            set
            {
                openIconField = value;
            }
        }
        private string iconField;
        [SerializeAttribute(true)]
        public string icon
        {
            get
            {
                return iconField;
            }
            set
            {
                iconField = value;
            }
        }
        private bool enableField = true;
        [SerializeAttribute(true)]
        public bool enable
        {
            get
            {
                return enableField;
            }
            set
            {
                enableField = value;
            }
        }
        /// <summary>
        /// Starts as an empty ArrayList; the setter can replace it with null, which the lookup and
        /// diff code check for.
        /// </summary>
        private IList childrenField = new System.Collections.ArrayList();
        [SerializeAttribute(true)]
        public IList children
        {
            get
            {
                return childrenField;
            }
            set
            {
                childrenField = value;
            }
        }
        /// <summary>
        /// Set only by Add, so a node placed directly into children has no Parent.
        /// </summary>
        private TALTANORTreeNode parent;
        public TALTANORTreeNode Parent
        {
            get { return parent; }
        }

        private object value;
        public object Value
        {
            get { return this.value; }
            set { this.value = value; }
        }
        private TreeNodeStatus status;
        public TreeNodeStatus Status
        {
            get { return status; }
            set { status = value; }
        }
        
        /// <summary>
        /// Use this instead of children.Add so that Parent is set, which TALTANORTreeUpdateNode and
        /// getParentsChain rely on.
        /// </summary>
        public void Add(TALTANORTreeNode child)
        {
            children.Add(child);
            child.parent = this;
        }

        public void Remove(TALTANORTreeNode child)
        {
            // The removed child's Parent still points at this node afterwards.
            children.Remove(child);
        }

        private string actionTypeField;
        [SerializeAttribute(true)]
        public string actionType
        {
            get { return actionTypeField; }
            set { actionTypeField = value; }
        }

        /// <summary>
        /// Serialized on its own and not derived from Parent; the update and privilege nodes fill
        /// it.
        /// </summary>
        private string parentIdField;
        [SerializeAttribute(true)]
        public string parentId
        {
            get { return parentIdField; }
            set { parentIdField = value; }
        }

        private bool delayLoadField;
        [SerializeAttribute(true)]
        public bool delayLoad
        {
            get { return delayLoadField; }
            set { delayLoadField = value; }
        }
        private bool hasStatusChangeField;
        [SerializeAttribute(true)]
        public bool hasStatusChange
        {
            set { hasStatusChangeField = value; }
            get { return hasStatusChangeField; }
        }
        

        /// <summary>
        /// index is the new node's position under its parent and is kept only on Added entries;
        /// Deleted and Updated entries get -1.
        /// </summary>
        public static void GetTreeNodeDiffInfo(TALTANORTreeNode oldNode, TALTANORTreeNode newNode, List<TALTANORTreeUpdateNode> nodeDiffList, int index)
        {
            // Cases: both null records nothing; only new is Added, without separate entries for
            // its descendants; only old is Deleted; the same id is Updated when Equals fails, and
            // then its children are compared; two non-null nodes with different ids record
            // nothing.
            if (newNode == null && oldNode == null)
            {
                return;                
            }
            else if ((newNode != null) && (oldNode == null))
            {
                //newNode
                nodeDiffList.Add(new TALTANORTreeUpdateNode(newNode, TALTANORTreeUpdateNodeType.Added, index));
            }
            else if ((newNode == null) && (oldNode != null))
            {
                //oldNode
                nodeDiffList.Add(new TALTANORTreeUpdateNode(oldNode, TALTANORTreeUpdateNodeType.Deleted, -1));
            }
            else if (newNode.id.Equals(oldNode.id))
            {
                //NewNode
                if (!newNode.Equals(oldNode))
                {
                    // The Updated entry is recorded before any entries for this node's children.
                    nodeDiffList.Add(new TALTANORTreeUpdateNode(newNode, TALTANORTreeUpdateNodeType.Updated, -1));
                }
                if (((newNode.children == null || newNode.children.Count == 0) &&
                 (oldNode.children == null || oldNode.children.Count == 0)))
                {

                }
                else if (newNode.children != null && newNode.children.Count > 0 &&
                  (oldNode.children == null || oldNode.children.Count == 0))
                {
                    
                        // The old node had no children, so every new child is Added at its own
                        // index.
                        for (int i = 0; i < newNode.children.Count; i++)
                        {
                            TALTANORTreeNode newChildNode = newNode.children[i] as TALTANORTreeNode;
                     
                            GetTreeNodeDiffInfo(null, newChildNode, nodeDiffList, i);
                        }                    
                }
                else if ((newNode.children == null || newNode.children.Count == 0) &&
                 oldNode.children != null && oldNode.children.Count > 0)
                {

                    // The new node has no children, so every old child is Deleted.
                    foreach (TALTANORTreeNode oldChildNode in oldNode.children)
                    {
                        GetTreeNodeDiffInfo(oldChildNode, null, nodeDiffList, -1);

                    }
                }
                else
                {
                    // Collects the ids of matched new children, so the second pass can find old
                    // children that are gone.
                    List<string> idList = new List<string>();
                    for (int i = 0; i < newNode.children.Count; i++)
                    {
                        TALTANORTreeNode newChildNode = newNode.children[i] as TALTANORTreeNode;
                        // Old [A, B] and new [B, C]: B matches the old B and recurses with index
                        // 0, C reaches the last old child unmatched and is Added at index 1, and
                        // A, absent from idList, is then Deleted.
                        for (int j = 0; j < oldNode.children.Count; j++)
                        {
                            TALTANORTreeNode oldChildNode = oldNode.children[j] as TALTANORTreeNode;
                           
                            // A child that only moved is matched by id and gets neither Added nor
                            // Deleted, so a change of order alone is not reported.
                            if (newChildNode.id.Equals(oldChildNode.id))
                            {
                                idList.Add(newChildNode.id);
                                GetTreeNodeDiffInfo(oldChildNode, newChildNode, nodeDiffList, i);
                                break;
                            }
                            else if (j == oldNode.children.Count - 1)
                            {
                                GetTreeNodeDiffInfo(null, newChildNode, nodeDiffList, i);
                            }
                        }
                    }

                    foreach (TALTANORTreeNode oldChildNode in oldNode.children)
                    {
                        if (!idList.Contains(oldChildNode.id))
                        {
                            GetTreeNodeDiffInfo(oldChildNode, null, nodeDiffList, -1);
                        }
                    }
                }
                
            }
        }
        /// <summary>
        /// Appends this id, then each ancestor's, so the list runs from this node up to the root;
        /// for R &gt; M &gt; X, X gives [X, M, R]. The walk follows Parent, which only Add sets.
        /// </summary>
        public void getParentsChain(System.Collections.Generic.List<string> chain)
        {
            chain.Add(this.id);
            if (null != this.Parent)
                this.Parent.getParentsChain(chain);
        }
    }

    /// <summary>
    /// privilege tree node
    /// </summary>
    public class TALTANORPrivilegeTreeNode : TALTANORTreeNode
    {
        /// <summary>
        /// init
        /// </summary>
        /// <param name="privilegePair"></param>
        public TALTANORPrivilegeTreeNode(KeyValuePair<Privilege,bool> privilegePair)
        {
            Privilege p = privilegePair.Key;

            // id uses the identifier's own ToString, while parentId uses the N format; the
            // selected flag comes from the pair's value.
            this.id = p.Identifier.ToString();
            this.parentId = p.ParentId.ToString("N");
            this.selected = privilegePair.Value;            
        }

        public TALTANORPrivilegeTreeNode(Guid id)
        {
            // The N format gives 32 hex digits with no hyphens or braces.
            this.id = id.ToString("N");
        }

        private bool selectedField;
        [SerializeAttribute(true)]
        public bool selected
        {
            get { return selectedField; }
            set { selectedField = value; }
        }
    }

    public class TALTANORTreeUpdateNode : TALTANORTreeNode
    {
        public TALTANORTreeUpdateNode(TALTANORTreeNode node, TALTANORTreeUpdateNodeType nodeType, int index)
        {
            // Copies the node's fields at the time the entry is made; children is the same list
            // object rather than a copy, so an Added entry carries its whole subtree.
            this.id = node.id;
            this.action = node.action;
            this.actionType = node.actionType;
            this.delayLoad = node.delayLoad;
            this.enable = node.enable;
            this.icon = node.icon;
            this.openicon = node.openicon;
            this.Status = node.Status;
            this.target = node.target;
            this.text = node.text;
            this.title = node.title;
            this.Value = node.Value;
            this.hasStatusChange = node.hasStatusChange;
            // Read from the live Parent, so it is set only for nodes linked through Add; otherwise
            // it is Guid.Empty in N form.
            if (node.Parent != null && node.Parent.id != null)
            {
                this.parentId = node.Parent.id;
            }
            else
            {
                this.parentId = Guid.Empty.ToString("N");
            }
            this.children = node.children;
            this.IndexOfAddedNode = index;
            this.NodeType = nodeType;

            // Holds the enum member's name, such as Added, next to the enum value.
            this.StringNodeType = this.NodeType.ToString();

            

        }
        private TALTANORTreeUpdateNodeType NodeTypeField; 
        [SerializeAttribute(true)]
        public TALTANORTreeUpdateNodeType NodeType
        {
            get { return NodeTypeField; }
            set { NodeTypeField = value; }
        }

        /// <summary>
        /// -1 means no position; the diff passes -1 for Deleted and Updated entries.
        /// </summary>
        private int indexOfAddedNodeField = -1;
        [SerializeAttribute(true)]
        public int IndexOfAddedNode
        {
            get { return indexOfAddedNodeField; }
            set { indexOfAddedNodeField = value; }
        }

        private string stringNodeTypeField = string.Empty;
        [SerializeAttribute(true)]
        public string StringNodeType
        {
            set { stringNodeTypeField = value; }
            get { return stringNodeTypeField; }
        }

       
        
    }
}
