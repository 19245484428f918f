/*
 * Builds the detail of one custom-object node: its relations whose target still resolves and,
 * recursively, the details of all its child nodes. The node id passes through ParameterList from
 * the constructor to QueryNodeDetail. Each child is handled by a new instance of this same
 * operation, so a branch three levels deep opens three nested transactions. Recursion stops at
 * nodes whose Nodes collection is empty.
 */
using ZenvoNor.Model;
using System;
using ZenvoNor.ConfigurationManagement;
using CustomObjectNodeDao = ZenvoNor.ConfigurationManagement.Dao.CustomObjectNode;
using CustomObjectRelationDao = ZenvoNor.ConfigurationManagement.Dao.CustomObjectRelation;
using BatchCollector = ZenvoNor.ConfigurationManagement.Dao.BatchCollector;
using System.Globalization;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// <para>usage：点击某个CustomObject时,在explorer中展示该CustomObject详细情况。
    /// Node的详细情况包括node基本信息中，还有node中节点关系情况列表和子Node的情况。</para>
    /// </summary>
    internal class QueryCustomObjectNodeDetail : OperationContract<CustomObjectNodeDetail>
    {
        /// <summary>
        /// Key shared by the constructor and QueryNodeDetail for the node id.
        /// </summary>
        private const string KEY_NODE_ID = "nodeId";

        /// <summary>
        /// 获取该操作所要求的权限
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.ReadOnly; }
        }

        /// <summary>
        /// 初始构造函数
        /// </summary>
        /// <param name="nodeId">node的Id</param>
        public QueryCustomObjectNodeDetail(Guid nodeId)
        {
            ParameterList[KEY_NODE_ID] = nodeId;
        }

        /// <summary>
        /// 根据传入的Id对应的详细情况
        /// </summary>
        /// <returns>包含指定NodeDetail详细内容的类</returns>
        protected override CustomObjectNodeDetail InvokeImpl()
        {
            return QueryNodeDetail();
        }

        /// <summary>
        /// 查询NodeDetail对象。
        /// 供QueryCustomObjectDetail调用。
        /// </summary>
        /// <returns>包含指定NodeDetail详细内容的类</returns>
        internal CustomObjectNodeDetail QueryNodeDetail()
        {
            // The cast relies on the constructor having stored a Guid under this key.
            Guid nodeId = (Guid)ParameterList[KEY_NODE_ID];

            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                CustomObjectNodeDao nodeDao = tran.GetDao<CustomObjectNodeDao>();
                CustomObjectNode node = nodeDao.Read(nodeId);

                // A missing node throws ArgumentException rather than returning null, and the
                // exception propagates up through every parent query.
                if (node == null)
                {
                    throw new ArgumentException(string.Format(
                        Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "CustomObjectNode"));
                }

                //补充node的基本信息和relation列表
                CustomObjectNodeDetail nodeDetail = new CustomObjectNodeDetail(node);

                CustomObjectRelationDao relationDao = tran.GetDao<CustomObjectRelationDao>();
                // Same resolution step as the object-level query: relations whose target is gone,
                // or whose setting keeps an empty Identifier, are skipped.
                BatchCollector collector = tran.GetDao<BatchCollector>();
                foreach (var rel in relationDao.EnumerateByObjectId(node.Identifier))
                {
                    dynamic relationTarget = collector.GetTargetModel(rel.TargetId, rel.TargetType);
                    // A relation whose target cannot be found is only logged as a warning, so one
                    // dangling relation does not fail the node.
                    if (relationTarget == null)
                    {
                        Logger.DebugLogging(DLevel.WARN, string.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessageSpecifyNotFound, rel.TargetId));
                        continue;
                    }

                    RelationSetting setting = new RelationSetting();
                    setting.Bound = rel.Bound;
                    CustomObjectUtility.SetTargetData(
                        relationTarget, rel.TargetType, ref setting);
                    if (!Guid.Empty.Equals(setting.Identifier))
                    {
                        nodeDetail.RelationSetting.Add(setting);
                    }
                }

                //补充child node信息
                foreach (CustomObjectNode child in node.Nodes)
                {
                    // Recursive call; a child's own children are filled in before the child is
                    // added here.
                    QueryCustomObjectNodeDetail query = new QueryCustomObjectNodeDetail(child.Identifier);
                    CustomObjectNodeDetail childNodeDetail = query.QueryNodeDetail();
                    // A child is added once per distinct Identifier; for example, if Nodes lists
                    // the same child twice, the second detail is built but discarded.
                    if (!nodeDetail.ChildNodeList.Exists(
                        c => object.Equals(c.CustomObjectNode.Identifier, childNodeDetail.CustomObjectNode.Identifier)))
                    {
                        nodeDetail.ChildNodeList.Add(childNodeDetail);
                    }
                }
                // Returned while the transaction is still open; it is disposed as the method
                // exits.
                return nodeDetail;
            }
        }
    }
}
