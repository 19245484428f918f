/*
 * Deletes load balancer group relation rows for one element through an adapter bound from the
 * session. It clears the rows where the element is the group side and the rows where it is the
 * target side.
 */
using System;
using ZenvoNor.ConfigurationManagement.Adapter.LoadBalancerGroupRelationTableAdapters;
using ZenvoNor.Model;
using LoadBalancerGroupRelationModel = ZenvoNor.Model.LoadBalancerGroupRelation;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class LoadBalancerGroupRelation : Relation<LoadBalancerGroupRelationModel>
    {
        internal LoadBalancerGroupRelation(Transaction session)
            : base(session)
        {
            TableAdapter = session.GetAdapter<TBL_LoadBalancerGroupRelationTableAdapter>();
        }

        /// <summary>
        /// Both deletes run in one ModifyModel call.
        /// </summary>
        public void DeleteRelated(Guid elementId)
        {
            ModifyModel(() =>
            {
                ((TBL_LoadBalancerGroupRelationTableAdapter)TableAdapter).DeleteByLBGroupId(elementId);

                ((TBL_LoadBalancerGroupRelationTableAdapter)TableAdapter).DeleteByTargetId(elementId);
            });
        }
    }
}
