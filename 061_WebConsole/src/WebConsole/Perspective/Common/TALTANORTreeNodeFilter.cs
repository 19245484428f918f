using System.Collections;
using WebConsole.Plugins;
using WebConsole.Serialize;

using ZenvoNor;
using WebConsole.Business;
using ZenvoNor.Model;

namespace WebConsole.Perspective.Common
{
    /// <summary>
    /// Hides tree nodes by identity. A node added once stays hidden for the life of this filter
    /// instance.
    /// </summary>
    public class TALTANORTreeNodeFilter : ITreeNodeFilter
    {
        IList invisableList = new ArrayList();

        /// <summary>
        /// An object that is not an TALTANORTreeNode is stored as null, so any later non-node object
        /// also counts as hidden.
        /// </summary>
        public virtual void SetTreeNodeInvisable(object obj)
        {
            TALTANORTreeNode node = obj is TALTANORTreeNode ? (TALTANORTreeNode)obj : null;
            // The Contains check keeps the list free of duplicates.
            if (!invisableList.Contains(node))
            {
                invisableList.Add(node);
            }
        }
		
        public virtual bool IsFiltered(object obj)
        {
            TALTANORTreeNode node = obj is TALTANORTreeNode ? (TALTANORTreeNode)obj : null;
            if (invisableList.Contains(node))
            {
                return true;
            }
            return false;
        }
    }
}
