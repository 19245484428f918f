namespace WebConsole.Business
{
    using System;
    using ZenvoNor.DataAccess;
    using ZenvoNor.UniversalConnector;
    using ZenvoNor;

    /// <summary>
    /// Interface defining API of tree node provider.
    /// </summary>
    public interface ITreeProviderManager
    {
        /// <summary>
        /// Enumerate the child tree node of target.
        /// </summary>
        /// <param name="targetIdentifier">target identifier.</param>
        /// <returns>tree node item collection.</returns>
        TreeNodeItem[] EnumerateChildTreeNodeItem(ViewType viewType, Guid targetIdentifier);

        /// <summary>
        /// Enumerate the top tree node item.
        /// </summary>
        /// <returns>tree node item collection.</returns>
        TreeNodeItem[] EnumerateTreeNodeItemTop(ViewType viewType);

        /// <summary>
        /// Enumerate all tree node item defined in tree.
        /// </summary>
        /// <returns>tree node item collection.</returns>
        TreeNodeItem[] EnumerateTreeNodeItemAll(ViewType viewType);

        /// <summary>
        /// Enumerate TALTANORNode
        /// </summary>
        /// <param name="NodeType">指定的Node类型</param>
        /// <returns>TALTANORNode集合</returns>
        TALTANORNode[] EnumerateTreeNode(NodeType NodeType);

        /// <summary>
        /// 根据父节点Id检索SSCNode
        /// </summary>
        /// <param name="parentId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        TALTANORNode[] EnumerateChildTALTANORNode(Guid parentId, ElementType type);

        /// <summary>
        /// 取出分组树中所有分组节点（不包含self defined tree、smart group tree）
        /// </summary>
        /// <returns></returns>
        TALTANORNode[] EnumerateAvailableGroupNode(ElementType type);

        /// <summary>
        /// 检索自定义对象的SSCNode
        /// </summary>
        /// <returns>TALTANORNode集合</returns>
        TALTANORNode[] EnumerateCustomObjectTreeNode();
    }
}
