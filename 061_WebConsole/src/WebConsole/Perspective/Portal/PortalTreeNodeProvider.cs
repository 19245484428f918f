using System;
using ZenvoNor;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using WebConsole.Business;
using WebConsole.Perspective.Common;
using WebConsole.Plugins;
using WebConsole.Serialize;
using WebConsole.Web.Util;

namespace WebConsole.Perspective.Portal
{
    public class PortalTreeNodeProvider : TALTANORTreeNodeProvider
    {
        /// <summary>
        /// Builds the portal tree from every group node the tree provider reports as available,
        /// then applies the node filter before wrapping the root in an TALTANORTree.
        /// </summary>
        public override TALTANORTree CreateTree()
        {
            TALTANORTreeNode root = NodeMaker.CreateTreeNode(ZenvoNor.DataAccess.ViewType.PortalView, "Root");
            // The root id is a fixed GUID in "N" format (32 hex digits, no braces or dashes), so
            // the root keeps the same id on every build.
            root.id = new Guid("{1AF5AFBF-8E32-4443-B526-B142E5BA711F}").ToString("N"); ;
            root.text = Resources.Messages.TreeNode_Portal_Root;
            //Get the ROOT node info.
            ITreeProviderManager treeProviderManager = TALTANORUtility.GetManagerByType(typeof(ITreeProviderManager).Name) as ITreeProviderManager;
            TALTANORNode[] nodes = treeProviderManager.EnumerateAvailableGroupNode(ElementType.Unknown);

            // Children are attached before filtering, so filtering sees the whole tree.
            CreateTreeByTALTANORNode(ViewType.PortalView, root, nodes);
            NodeFilter(root);

            TALTANORTree taltanorTree = new TALTANORTree();
            taltanorTree.rootnode = root;
            return taltanorTree;
        }
    }
}
