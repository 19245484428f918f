/*
 * Assembles the detail view of one custom object: its basic data, the relations whose target still
 * resolves, and the detail of each of its top-level nodes. The constructor stores the id in
 * ParameterList and QueryObjectDetail reads it back, so InvokeImpl and a direct call from another
 * operation give the same result. The object and its relations are read in one transaction, while
 * each node query opens its own nested one.
 */
using ZenvoNor.Model;
using System;
using ZenvoNor.ConfigurationManagement;
using CustomObjectDao = ZenvoNor.ConfigurationManagement.Dao.CustomObject;
using CustomObjectRelationDao = ZenvoNor.ConfigurationManagement.Dao.CustomObjectRelation;
using BatchCollector = ZenvoNor.ConfigurationManagement.Dao.BatchCollector;
using System.Globalization;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// <para>usage：点击某个CustomObject时,在explorer中展示该CustomObject详细情况。
    /// CustomObject的详细情况包括基本信息、关系列表以及所有Node的情况。</para>
    /// </summary>
    internal class QueryCustomObjectDetail : OperationContract<CustomObjectDetail>
    {
        /// <summary>
        /// Key under which the constructor stores the object id and QueryObjectDetail reads it
        /// back.
        /// </summary>
        private const string KEY_CUSTOMOBJECT_ID = "customObjectId";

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
        /// <param name="customObjectId">CustomObject的Id</param>
        public QueryCustomObjectDetail(Guid customObjectId)
        {
            ParameterList[KEY_CUSTOMOBJECT_ID] = customObjectId;
        }

        /// <summary>
        /// 根据傳入的的Id对应的详细情况
        /// </summary>
        /// <returns>包含CustomObjectDetail详細内容的类</returns>
        protected override CustomObjectDetail InvokeImpl()
        {
            return QueryObjectDetail();
        }

        /// <summary>
        /// 根据傳入的的Id对应的详细情况
        /// </summary>
        /// <returns>包含CustomObjectDetail详細内容的类</returns>
        internal CustomObjectDetail QueryObjectDetail()
        {
            // The cast relies on the constructor having stored a Guid under this key.
            Guid customObjectId = (Guid)ParameterList[KEY_CUSTOMOBJECT_ID];

            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                CustomObjectDao customObjectDao = tran.GetDao<CustomObjectDao>();
                CustomObject customObject = customObjectDao.Read(customObjectId);

                // A missing object throws instead of returning null, so a caller's null check
                // never covers this case.
                if (customObject == null)
                {
                    throw new ArgumentException(string.Format(
                        Culture, Resource.ArgumentExceptionMessageSpecifyNotFound,"CustomObject"));
                }

                //补充CustomObject的基本信息
                CustomObjectDetail customObjectDetail = new CustomObjectDetail(customObject);

                //补充CustomObject的关系列表
                CustomObjectRelationDao relationDao = tran.GetDao<CustomObjectRelationDao>();
                // The collector resolves each relation's target from its id and target type into a
                // model object.
                BatchCollector collector = tran.GetDao<BatchCollector>();

                foreach (var rel in relationDao.EnumerateByObjectId(customObject.Identifier))
                {
                    // Declared dynamic so the target can be any model type; SetTargetData receives
                    // it together with the target type.
                    dynamic relationTarget = collector.GetTargetModel(rel.TargetId, rel.TargetType);
                    // A relation whose target no longer exists is logged as a warning and left
                    // out, rather than failing the whole query.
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
                    // A setting whose Identifier is still Guid.Empty after SetTargetData is
                    // dropped, so only settings given a real id are listed.
                    if (!Guid.Empty.Equals(setting.Identifier))
                    {
                        customObjectDetail.RelationSetting.Add(setting);
                    }
                }
                //补充nodeDetail信息
                foreach (CustomObjectNode node in customObject.Nodes)
                {
                    // Each top-level node is expanded by its own query, which in turn recurses
                    // into that node's children.
                    QueryCustomObjectNodeDetail query = new QueryCustomObjectNodeDetail(node.Identifier);
                    // Throws if a node listed on the object cannot be read, which aborts the whole
                    // object detail.
                    CustomObjectNodeDetail nodeDetail = query.QueryNodeDetail();
                    if (nodeDetail != null)
                    {
                        customObjectDetail.NodeDetailList.Add(nodeDetail);
                    }
                }
                return customObjectDetail;
            }
        }
    }
}
