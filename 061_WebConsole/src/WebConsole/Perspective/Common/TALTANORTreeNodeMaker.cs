/*
 * Creates console tree nodes in three ways: from any object, from a view type plus a node name, or
 * from a view type plus a TALTANORNode. The object path looks up a tree resource for the view type
 * and object. It then either hands off to that resource's own node maker or builds a plain node
 * with the resource's "Normal" icon and the object as its value. The name path always builds the
 * node itself, and the TALTANORNode path hands off wholly to TALTANORTreeUtil.
 */
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using WebConsole.Plugins;
using WebConsole.Serialize;

namespace WebConsole.Perspective.Common
{
    /// <summary>
    /// TALTANORTreeNodeMaker
    /// </summary>
    public class TALTANORTreeNodeMaker : DefaultTreeNodeMaker
    {
        /// <summary>
        /// CreateTreeNode
        /// </summary>
        /// <param name="viewType"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override TALTANORTreeNode CreateTreeNode(object viewType, object obj)
        {
            TALTANORTreeNode retNode = null;

            // 対象オブジェクトから作成する
            retNode = CreateTreeNodeByTargetObject(viewType, obj);

            return retNode;
        }

        #region Static Method

        /// <summary>
        /// 対象オブジェクトからノードを生成します。
        /// </summary>
        /// <param name="viewType"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static TALTANORTreeNode CreateTreeNodeByTargetObject(object viewType, object obj)
        {
            // Stays null when no tree resource matches, so CreateTreeNode(object, object) returns
            // null for objects without a resource.
            TALTANORTreeNode retNode = null;
            ITreeNodeResource treeResource = TALTANORTreeUtil.GetTreeResource(viewType, obj);
            if (null != treeResource)
            {
                ITreeNodeMaker maker = treeResource.NodeMaker;
                if (null == maker)
                {
                    retNode = new TALTANORTreeNode();
                    retNode.icon = treeResource.TreeIcons["Normal"];
                    retNode.Value = obj;
                }
                else
                {
                    // A resource that supplies its own maker decides the node's icon and value, so
                    // the Normal-icon default is not applied in that case.
                    retNode = maker.CreateTreeNode(viewType, obj);
                }
            }

            return retNode;
        }

        #endregion Static Method


        public override TALTANORTreeNode CreateTreeNode(ViewType viewType, string nodeName)
        {
            ITreeNodeResource res = TALTANORTreeUtil.GetTreeResource(viewType, nodeName);
            // Here Value holds the node name string itself rather than a model object.
            return new TALTANORTreeNode()
            {
                icon = res.TreeIcons["Normal"],
                Value = nodeName
            };
        }

        public override TALTANORTreeNode CreateTreeNode(ViewType viewType, TALTANORNode node)
        {
            return TALTANORTreeUtil.CreateTreeNode(viewType, node);
        }
    }
}
