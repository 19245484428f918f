/*
 * Gives data access to routing relations: the constructor takes the routing relation table adapter
 * from the session, and DeleteRelated removes relation rows that reference an element.
 */
using System;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.Model;
using Adapter = ZenvoNor.ConfigurationManagement.Adapter;
 
namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class RoutingRelation : Relation<global::ZenvoNor.Model.RoutingRelation>
    {
        internal RoutingRelation(Transaction session)
            : base(session)
        {
            TableAdapter = session
                .GetAdapter<Adapter.RoutingRelationTableAdapters.TBL_RoutingRelationTableAdapter>();
        }
 
        /// <summary>
        /// 指定要素が含まれるリレーションを全て削除します
        /// </summary>
        public void DeleteRelated(Guid elementId)
        {
            // Both deletes go through one ModifyModel call, so rows where the element is the
            // routing side and rows where it is the target side are removed together.
            ModifyModel(() =>
            {
                ((Adapter.RoutingRelationTableAdapters.TBL_RoutingRelationTableAdapter)TableAdapter).DeleteByRoutingId(elementId);
                ((Adapter.RoutingRelationTableAdapters.TBL_RoutingRelationTableAdapter)TableAdapter).DeleteByTargetId(elementId);
            });
        }
    }
}
