/*
 * Default node maker: each of the five CreateTreeNode overloads returns null and both After hooks
 * do nothing, so a subclass overrides only the steps it needs.
 */
using System;
using WebConsole.Serialize;
using ZenvoNor.UniversalConnector;
using ZenvoNor.DataAccess;
namespace WebConsole.Plugins
{
	public class DefaultTreeNodeMaker : ITreeNodeMaker
	{
        public virtual  TALTANORTreeNode CreateTreeNode()
        {
            return null;
        }

        /// <summary>
        /// Any overload a subclass leaves alone yields null, so a caller of these methods gets no
        /// node rather than an exception.
        /// </summary>
        public virtual TALTANORTreeNode CreateTreeNode(Object obj)
        {
            return null;
        }

        public virtual void AfterCreateNode(TALTANORTreeNode node)
        {
        }

        public virtual void AfterAppendToParentNode(TALTANORTreeNode node)
        {
  
        }

        public virtual TALTANORTreeNode CreateTreeNode(object treeIdentifier, Object obj)
        {
            return null;
        }
        public virtual TALTANORTreeNode CreateTreeNode(ViewType viewType, string nodeName)
        {
            return null;
        }

        public virtual TALTANORTreeNode CreateTreeNode(ViewType viewType, TALTANORNode node)
        {
            return null;
        }
	}
}
